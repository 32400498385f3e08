/*
 * Registers a new implement through two commands: one where the repository assigns the identity,
 * and one where the caller supplies it. Both convert the request into Atributos and run
 * PreValidacao, which stops at the first failed check and returns a single error event. The shared
 * private Handle then builds the aggregate, applies the optional width and maneuver time, and adds
 * it inside a unit of work. It reports ImplementoCadastrado with the values read back from the
 * aggregate.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Implementos
{
    internal sealed class CasoUsoCadastrarImplemento
         : CommandHandler<CadastrarImplemento>,
           CommandHandler<CadastrarImplementoComIdentidade>
    {
        private readonly RepositorioImplemento repositorioImplemento;
        private readonly RepositorioTipoImplemento repositorioTipoImplemento;
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarImplemento(
            RepositorioImplemento repositorioImplemento,
            RepositorioTipoImplemento repositorioTipoImplemento,
            RepositorioEmpresa repositorioEmpresa,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioImplemento = repositorioImplemento;
            this.repositorioTipoImplemento = repositorioTipoImplemento;
            this.repositorioEmpresa = repositorioEmpresa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarImplemento request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.TipoImplemento, request.Empresa, request.Nome, request.Largura, request.TempoManobra);

            var erros = await PreValidacao(atributos, cancellationToken)
                .NoSync();
            if (erros != null)
                return erros;

            // A new identity is requested only after validation passes, so a rejected request
            // never asks the repository for one.
            var identidade = await repositorioImplemento.CriarNovaIdentidade(cancellationToken)
                .NoSync();
            return await Handle(identidade, atributos, cancellationToken)
                .NoSync();
        }
        /// <summary>
        /// The caller supplies the identity here, so the implement is created only if no existing
        /// implement already has it.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarImplementoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.TipoImplemento, request.Empresa, request.Nome, request.Largura, request.TempoManobra);

            var erros = await PreValidacao(atributos, cancellationToken)
                .NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeImplemento(request.Identidade);
            // This check runs after PreValidacao, so a request with both a duplicate name and a
            // duplicate identity reports only NomeImplementoJaExiste.
            var identidadeEncontrada = await repositorioImplemento.Existe(identidade, cancellationToken)
                .NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeImplementoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken)
                .NoSync();
        }
        /// <summary>
        /// Returns null when every check passes, otherwise one event for the first failure, in this
        /// order: name taken, type missing, company missing. For example, a taken name together
        /// with an unknown company yields only NomeImplementoJaExiste.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioImplemento.NomeExiste(atributos.Nome, cancellationToken)
                .NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeImplementoJaExiste(atributos.Nome.Valor));

            var tipoImplementoFoiEncontrado = await repositorioTipoImplemento.Existe(atributos.TipoImplemento, cancellationToken)
                .NoSync();
            if (!tipoImplementoFoiEncontrado)
                return Resultado.Evento(new TipoImplementoNaoEncontrado(atributos.TipoImplemento.Valor));

            var empresaFoiEncontrada = await repositorioEmpresa.Existe(atributos.Empresa, cancellationToken)
                .NoSync();
            if (!empresaFoiEncontrada)
                return Resultado.Evento(new EmpresaNaoEncontrada(atributos.Empresa.Valor));

            return null;
        }
        /// <summary>
        /// Shared by both public handlers once the identity is settled; it creates, saves and
        /// reports the implement.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadeImplemento identidade,
            Atributos atributos,
            CancellationToken cancellationToken)
        {
            var implemento = new Implemento(
                identidade,
                atributos.TipoImplemento,
                atributos.Nome,
                atributos.Empresa);

            // Width and maneuver time are applied only when given, and the events returned by
            // these calls are discarded.
            if (atributos.Largura.HasValue)
                implemento.AlterarLargura(atributos.Largura);

            if (atributos.TempoManobra.HasValue)
                implemento.AlterarTempoManobra(atributos.TempoManobra);

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // Adicionar, not Salvar, is used because the implement is new; Begin must come
                // before it and Commit after.
                await repositorioImplemento.Adicionar(implemento, unitOfWork.Context)
                    .NoSync();
                unitOfWork.Commit();
            }
            // The event fields are read from the aggregate after the optional changes, so an
            // absent width or time appears as null.
            return Resultado.Evento(new ImplementoCadastrado(
                implemento.Identidade.Valor,
                implemento.TipoImplemento.Valor,
                implemento.Nome.Valor,
                implemento.Empresa.Valor,
                implemento.Largura?.Value,
                implemento.TempoManobra?.Value));
        }

        /// <summary>
        /// Holds the request's primitive fields converted once into domain value types, so both
        /// command shapes share the same validation and creation path.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeTipoImplemento TipoImplemento;
            public readonly IdentidadeEmpresa Empresa;
            public readonly NomeEntidade Nome;
            public readonly Metre? Largura;
            public readonly Second? TempoManobra;

            /// <summary>
            /// Wraps each raw value in its value type; nullable width and time stay null when
            /// absent, for example largura 3.0 becomes a Metre of 3.0 and null stays null.
            /// </summary>
            public Atributos(int tipoImplemento, int empresa, string nome, float? largura, float? tempoManobra)
            {
                TipoImplemento = new IdentidadeTipoImplemento(tipoImplemento);
                Empresa = new IdentidadeEmpresa(empresa);
                Nome = new NomeEntidade(nome);
                Largura = largura.HasValue ? new Metre(largura.Value) : (Metre?)null;
                TempoManobra = tempoManobra.HasValue ? new Second(tempoManobra.Value) : (Second?)null;
            }
        }
    }
}
