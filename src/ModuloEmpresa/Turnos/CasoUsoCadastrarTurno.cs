/*
 * Registers a shift for a company. Two commands are accepted: one where the repository issues the
 * new identity and one where the caller supplies it. Both convert the request into Atributos and
 * run the same validation: the name must be unused and the company must exist. Both then finish in
 * a shared private Handle that builds the Turno, adds it in one unit of work and reports the
 * stored values. Any failed check returns a single event instead of throwing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoTurno;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Time;
using Solribex.Mathematics.Model.TimeDate;
using Eventos = Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos.Eventos;
using EventosEmpresa = Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Turnos
{
    internal sealed class CasoUsoCadastrarTurno : CommandHandler<CadastrarTurno>,
                                                  CommandHandler<CadastrarTurnoComIdentidade>
    {
        private readonly RepositorioTurno repositorioTurno;
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarTurno(RepositorioTurno repositorioTurno,
                                     RepositorioEmpresa repositorioEmpresa,
                                     UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTurno = repositorioTurno;
            this.repositorioEmpresa = repositorioEmpresa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTurno request, CancellationToken cancellationToken)
        {
            // The raw request fields are converted once, so validation and construction work on
            // the same domain values.
            var atributos = new Atributos(request.Nome, request.Empresa, request.HoraInicio, request.HoraFim);

            var erros = await PreValidation(atributos, cancellationToken).NoSync();
            if (erros != null) return erros;

            // A new identity is requested only after validation passes, so a rejected request
            // never calls CriarNovaIdentidade.
            IdentidadeTurno identidade = await repositorioTurno.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTurnoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.Empresa, request.HoraInicio, request.HoraFim);

            var erros = await PreValidation(atributos, cancellationToken).NoSync();
            if (erros != null) return erros;

            var identidade = new IdentidadeTurno(request.Identidade);

            // With a caller-supplied identity, uniqueness has to be checked explicitly. This check
            // runs after the name and company checks, so a request that breaks several rules
            // reports only the first failure.
            bool identidadeEncontrada = await repositorioTurno.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada) return Resultado.Evento(new Eventos.IdentidadeTurnoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null when every check passes and a one-event result otherwise, and callers treat
        /// any non-null value as the final answer. The name is checked before the company, so a
        /// duplicate name is reported even when the company is also missing.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidation(Atributos atributos,
                                                                    CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioTurno.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado) return Resultado.Evento(new Eventos.NomeTurnoJaExiste(atributos.Nome.Valor));

            bool empresaFoiEncontrada = await repositorioEmpresa.Existe(atributos.Empresa, cancellationToken).NoSync();
            if (!empresaFoiEncontrada)
                return Resultado.Evento(new EventosEmpresa.EmpresaNaoEncontrada(atributos.Empresa.Valor));

            return null;
        }

        /// <summary>
        /// The final step shared by both commands builds the Turno from the given identity and
        /// attributes and adds it inside a single unit of work.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTurno identidade,
                                                             Atributos atributos,
                                                             CancellationToken cancellationToken)
        {
            var turno = new Turno
            (
                identidade,
                atributos.Nome,
                atributos.Empresa,
                atributos.Inicio, 
                atributos.Fim
            );

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioTurno.Adicionar(turno, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // Start and end are sent back as hours counted from midnight, read from the stored
            // Turno. An input of 7.5 is stored as 07:30 and reported as 7.5 again.
            return Resultado.Evento
            (
                new Eventos.TurnoCadastrado
                (
                    turno.Identidade.Valor,
                    turno.Nome.Valor,
                    turno.Empresa.Valor,
                    turno.Inicio.TotalMilliseconds.ToHour().Value,
                    turno.Fim.TotalMilliseconds.ToHour().Value
                )
            );
        }

        /// <summary>
        /// A read-only value type holding the converted request fields. Its constructor performs
        /// every conversion, so those happen before any repository call.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly IdentidadeEmpresa Empresa;
            public readonly TimeOfDay Inicio;
            public readonly TimeOfDay Fim;

            public Atributos(string nome, int empresa, float inicio, float fim)
            {
                Nome = new NomeEntidade(nome);
                Empresa = new IdentidadeEmpresa(empresa);
                // Hours arrive as fractional floats counted from midnight: 7.5 becomes Hour(7.5)
                // and then a time of day of 07:30.
                Inicio = TimeOfDay.FromTimeElapsedFromMidnight(new Hour(inicio));
                Fim = TimeOfDay.FromTimeElapsedFromMidnight(new Hour(fim));
            }
        }
    }
}
