/*
 * Registers a new planning through two commands, one that lets the repository generate the
 * identity and one that supplies it. Both entry points first reject a duplicate name. The
 * supplied-identity path also rejects an identity that already exists. Both then share a private
 * step that builds the aggregate and adds it in a unit of work.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.Planejamentos
{
    internal sealed class CasoUsoCadastrarPlanejamento : CommandHandler<CadastrarPlanejamento>, CommandHandler<CadastrarPlanejamentoComIdentidade>
    {
        private readonly RepositorioPlanejamento repositorioPlanejamento;

        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarPlanejamento(RepositorioPlanejamento repositorioPlanejamento,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioPlanejamento = repositorioPlanejamento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarPlanejamento request,
            CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            // PreValidacao returns null when the name is free and an error event otherwise, so
            // only a non-null result stops registration.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null) return erros;

            // A fresh identity is requested only after the name check passes.
            var identidade = await repositorioPlanejamento.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarPlanejamentoComIdentidade request,
            CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null) return erros;

            var identidade = new IdentidadePlanejamento(request.Identidade);

            // The identity check comes after the name check, so a request with both a duplicate
            // name and an existing identity reports only the name.
            var identidadeEncontrada =
                await repositorioPlanejamento.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada) 
                return Resultado.Evento(new IdentidadePlanejamentoJaExiste(request.Identidade));

            // This compiles only because CadastrarPlanejamentoComIdentidade can be passed where
            // the private overload expects CadastrarPlanejamento.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// This is a shared uniqueness check for both commands. It yields either a single
        /// NomePlanejamentoJaExiste event or default (null), meaning no error.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos,
            CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioPlanejamento.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado) 
                return Resultado.Evento(new NomePlanejamentoJaExiste(atributos.Nome.Valor));

            return default;
        }

        /// <summary>
        /// Builds the aggregate and adds it with Adicionar inside a begun unit of work, then
        /// commits. An exception from Adicionar skips Commit, but disposal still happens.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadePlanejamento identidade,
            Atributos atributos, CadastrarPlanejamento request, CancellationToken cancellationToken)
        {
            var planejamento = new Planejamento(identidade, atributos.Nome);

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioPlanejamento.Adicionar(planejamento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event is read back from the new aggregate, so it reflects the identity and name
            // as stored on it.
            return Resultado.Evento(new PlanejamentoCadastrado(planejamento.Identidade.Valor,
                planejamento.Nome.Valor));
        }

        /// <summary>
        /// Wraps the raw name into a NomeEntidade once, so validation and construction use the same
        /// value object.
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
