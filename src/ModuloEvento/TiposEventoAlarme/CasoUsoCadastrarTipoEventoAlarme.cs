/*
 * Registers a new alarm event type, either with an identity the repository generates or with one
 * the caller supplies. Both entry points wrap the name in Atributos, run the shared name check in
 * PreValidacao and settle the identity. They then hand off to the private Handle, which builds the
 * aggregate and adds it inside a unit of work. Every rejection is returned as a single event
 * rather than thrown.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoAlarme;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using System.Threading;
using System.Threading.Tasks;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoAlarme
{
    internal sealed class CasoUsoCadastrarTipoEventoAlarme
        : CommandHandler<CadastrarTipoEventoAlarme>,
          CommandHandler<CadastrarTipoEventoAlarmeComIdentidade>
    {
        private readonly RepositorioTipoEventoAlarme repositorioTipoEventoAlarme;
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarTipoEventoAlarme(RepositorioTipoEventoAlarme repositorioTipoEventoAlarme,
            RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoEventoAlarme = repositorioTipoEventoAlarme;
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }


        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(CadastrarTipoEventoAlarme request, CancellationToken cancellationToken)
        {
            // Building Atributos turns the raw string into a NomeEntidade once, so the check and
            // the new aggregate use the same value.
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            // PreValidacao signals success with null; any non-null result is the rejection,
            // returned as is.
            if (erros != null) return erros;

            // A new identity is requested only after the name has passed, so a rejected request
            // draws none.
            var identidade = await repositorioTipoEventoAlarme.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(CadastrarTipoEventoAlarmeComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            // The name is checked before the supplied identity, so a request whose name and
            // identity both already exist gets only the name-already-exists event.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null) return erros;

            var identidade = new IdentidadeTipoEventoAlarme(request.Identidade);

            var identidadeEncontrado = await repositorioTipoEventoAlarme.Existe(identidade, cancellationToken).NoSync();

            // A supplied identity that already exists is answered with an event, and nothing is
            // added.
            if (identidadeEncontrado) return Resultado.Evento(new IdentidadeTipoEventoAlarmeJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns the name-taken event list, or null when the name is free; callers must test for
        /// null before continuing.
        /// </summary>
        private async Task<System.Collections.Generic.IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioTipoEventoAlarme.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado) return Resultado.Evento(new NomeTipoEventoAlarmeJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(IdentidadeTipoEventoAlarme identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            var tipoEvento = new TipoEventoAlarme(identidade, atributos.Nome);

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoEventoAlarme.Adicionar(tipoEvento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event reads identity and name back from the created aggregate, not from the
            // request.
            return Resultado.Evento(new TipoEventoAlarmeCadastrado(tipoEvento.Identidade.Valor, tipoEvento.Nome.Valor));
        }

        /// <summary>
        /// Readonly struct holding the converted inputs that each public handler passes to
        /// PreValidacao and the shared Handle.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;

            public Atributos(string nome)
            {
                Nome = new NomeEntidade(nome);
            }
        }
    }
}
